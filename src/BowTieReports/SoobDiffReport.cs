using System;
using Tordaza.BowTieXP.Data;
using Ralnono.Reporting;
using Ralnono.OpenXml.Docx;
using System.Collections;

namespace BowTieReports
{
    /// <summary>
    /// Word report of the differences between two SOOB matrices. Matching left and right entries
    /// are written side by side, and nested entries are indented by extra padding cells.
    /// </summary>
    public sealed class SoobDiffReport : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria
    {
        #region Member Variables

        SoobMatrix m_LeftMatrix = null;
        SoobMatrix m_RightMatrix = null;
        SoobMatrixComparer.Section[] m_ComparisonResult = null;

        #endregion

        #region Constructor

        private SoobDiffReport()
            : this(BowTieReportSectionBase.CreateEmptyCaseFile())
        {
        }

        public SoobDiffReport(BowTieCaseFile bowTieCaseFile)
            : base(bowTieCaseFile)
        {
            this.InList = false;
        }

        #endregion

        #region IReport overrides

        public override string Title
        {
            get
            {
                return ReportStrings.RptSoobDiffs_Title;
            }
        }

        public override string Category
        {
            get
            {
                return ReportStrings.Report_Category_Soob; // There is no "non-specific" category, so make a report specific category
            }
        }

        public override string Description
        {
            get { return ""; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses
        {
            get
            {
                // The array holds one element: the bitwise OR of the three license flags.
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Advanced };
            }
        }

        public override string ReportName
        {
            get { return StringTable.GetResourceString(395549); }
        }

        #endregion

        #region IReport methods

        /// <summary>
        /// Uses whatever matrices and sections were last assigned through the properties.
        /// </summary>
        public override void GenerateReport()
        {         
            // We dont need to validate anything here, since we fire the report through the comparer. However, we need to pass it the section. 
            ReportDiffsToDocx(m_LeftMatrix, m_RightMatrix, m_ComparisonResult);
        }

        #endregion

        #region IHasTreeViewFilterTopLevelCriteria

        public Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {

            get
            {
                // We dont need any risks at all to generate this report. All we need are the SOOB Matrix.
                TreeViewFilterTopLevelCrit topLevelCriteric = new TreeViewFilterTopLevelCrit();
                topLevelCriteric.Required = new Type[] {
                    typeof(SoobMatrixContainer), typeof(OperationsAndRisksContainer)
                };

                return topLevelCriteric;
            }
        }

        public Tordaza.BowTieXP.Data.SoobMatrix LeftMatrix
        {
            get
            {
                return m_LeftMatrix;
            }
            set
            {
                m_LeftMatrix = value;
            }
        }
        public Tordaza.BowTieXP.Data.SoobMatrix RightMatrix
        {
            get
            {
                return m_RightMatrix;
            }
            set
            {
                m_RightMatrix = value;
            }
        }
        public Tordaza.BowTieXP.Data.SoobMatrixComparer.Section[] Sections
        {
            get
            {
                return m_ComparisonResult;
            }
            set
            {
                m_ComparisonResult = value;
            }
        }
        #endregion

        #region Creating the Report

        /// <summary>
        /// Report details of differences between SOOB Matrices to Microsoft Word File, after a BeforeAndAfterTreeView compare was done.
        /// </summary>
        /// <param name="comparisonResult"></param>
        private void ReportDiffsToDocx(SoobMatrix sobMatrix1, SoobMatrix sobMatrix2, SoobMatrixComparer.Section[] comparisonResult)
        {

            // If either matrix or the section array is null, no document is created or opened. The
            // properties must therefore be set before Generate runs.
            if (sobMatrix1 != null && sobMatrix2 != null && comparisonResult != null)
            {
                DocxHelper docX = DocxHelperFactory.CreateDocxHelper();

                // The file name comes from a unique temp path plus the formatter's own extension.
                string outputfile = BowTieReportSectionBase.GenerateOutputFileName() + docX.FileExtension;
                
                // We now reduce the section results down to the ones we are interested in. We don't want to print all
                // Sections to our Report.
                ArrayList unfilteredSectionsToPrint = new ArrayList();

                // First, cull the sections that have differences in them
                foreach (SoobMatrixComparer.Section section in comparisonResult)
                {
                    // Sections with no CompareInfos are dropped. The summary list and the body
                    // both number this filtered list from 1, so their numbers match.
                    if (section.CompareInfos.Length > 0)
                    {
                        unfilteredSectionsToPrint.Add(section);
                    }
                }                

                // Title
                string caseFileName1 = sobMatrix1.OwningBowTieCaseFile.ToTerm(ReportStrings.RptSoobDiffs_SubTitle);
                docX.CaseFileName = caseFileName1;
                docX.SetFontBaseProperties(7);

                DocxHelperFactory.InitializeDocument(docX, true);

                ArrayList filterInformation = new ArrayList();
                filterInformation.Add("");
                filterInformation.Add(string.Format(ReportStrings.RptSoobDiffs_LeftMatrix0FromCaseFile1, sobMatrix1.Name, sobMatrix1.OwningBowTieCaseFile.LastKnownPath));                
                filterInformation.Add(string.Format(ReportStrings.RptSoobDiffs_RightMatrix0FromCaseFile1, sobMatrix2.Name, sobMatrix2.OwningBowTieCaseFile.LastKnownPath));
                
                filterInformation.Add("");

                ArrayList sectionDescriptions = filterInformation;

                if (unfilteredSectionsToPrint.Count > 0)
                {
                    // Then some differences were found.
                    sectionDescriptions.Add(ReportStrings.RptSoobDiffs_EncounteredDifferences);
                    sectionDescriptions.Add("");

                    int sectionNumToPrint = 1;
                    foreach (SoobMatrixComparer.Section section in unfilteredSectionsToPrint)
                    {
                        sectionDescriptions.Add(sectionNumToPrint.ToString() + @") " + section.SectionTitleLeft);
                        sectionNumToPrint++;
                    }

                }
                else
                {
                    // Otherwise, tell
                    sectionDescriptions.Add(ReportStrings.RptCaseFileDiffs_NoDifferencesFound);
                }

                docX.SetFont(docX.FontNormal);
                foreach (string descriptionLine in sectionDescriptions)
                {
                    docX.Write(descriptionLine);
                    docX.NewLine();
                }
               

                // The body loop walks the filtered list. When no section had differences, nothing
                // is written here.
                if (comparisonResult.Length > 0)
                {
                    int sectionNumToPrint = 1;

                    // Report each section on a different page.
                    foreach (SoobMatrixComparer.Section section in unfilteredSectionsToPrint)
                    {
                        docX.NewLine();
                        
                        docX.SetFont(docX.FontHeader2);
                        docX.Write(sectionNumToPrint.ToString() + @") " + section.SectionTitleLeft);
                        
                        sectionNumToPrint++;

                        docX.NewLine();
                        docX.SetFont(docX.FontNormal);
                        docX.NewLine();

                        // Each top-level CompareInfo starts at recursion level 0, meaning no
                        // padding cells.
                        foreach (SoobMatrixComparer.CompareInfo compInfo in section.CompareInfos)
                        {
                            WriteCompareInfo(compInfo, 0, docX);
                        }
                    }
                }

                // The document must be saved before it can be opened.
                docX.SaveDocument(outputfile);
                FinishReport(outputfile);
            }
        }

        private void WriteCompareInfo(SoobMatrixComparer.CompareInfo compInfo, int recursionLevel, DocxHelper docx)
        {
            // Layout is [left padding x level][left text][right padding x level][right text]. At
            // level 2 that is 6 cells: 0 and 1 pad, 2 is left text, 3 and 4 pad, 5 is right text.
            // Widths are 2+2+46+2+2+46 = 100 percent.
            int numberOfCells = (recursionLevel * 2) + 2; // One pair for every level of recursion plus the ones for this level.

            int columnWithRecommendedWidth = 2; // Max space ta, percentile.
            int cellForLeftText = recursionLevel;
            // The right text cell sits after the left text cell and its own padding cells, so both
            // texts are indented by the same number of cells.
            int cellForRightString = (recursionLevel * 2) + 1;

            // Correct widths if we are nested too deep and we have no more space for our columns.
            if ((recursionLevel * 2) * columnWithRecommendedWidth > 100)
            {
                columnWithRecommendedWidth = 1; // We need nesting this deep anymore than 50 levels to get that much information. This will never happen in practice.                
            }
           
            // Each text cell takes half the row minus its side's padding. With 1 percent padding
            // from level 26 upward, level 26 gives 24 percent per text cell and 52 percent of
            // padding. Past level 50 this turns negative, so the check below falls back to 10
            // percent.
            int widthOfPaddingCell = 50 - (recursionLevel * columnWithRecommendedWidth);
            if (widthOfPaddingCell < 0) // Can happen if we get funky with the nesting, but make the column widths small
            {
                widthOfPaddingCell = 10; // As long as we don't error. Show what we can at 10% width.
            }
            
            Cell[] cells = Cell.GetNewCells(numberOfCells); // First the paddings, then column width amongst each other
           
            // Set cell widths for the eventual data cells.
            if (recursionLevel > 0)
            {            
                for (int cellNum = 0; cellNum < recursionLevel; cellNum++)
                {
                    cells[cellNum].WidthPerc = columnWithRecommendedWidth;                    
                    // Right-side padding cells start just after the left text cell.
                    cells[recursionLevel + 1 + cellNum].WidthPerc = columnWithRecommendedWidth;
                }                
            }

            cells[cellForLeftText].WidthPerc = widthOfPaddingCell;
            cells[cellForRightString].WidthPerc = widthOfPaddingCell;


            // Now set the data. Since we are the comparer, we have all the data. It's up to
            // the render to determine exactly what is to be shown, though. We will give all the information
            // that needs to be shown, and the render will just have to determine what to do with it.

            // Left Side:
            string leftText = "";
            string rightText = "";

            string leftSectionDescription = compInfo.SectionLeft;
            string rightSectionDescription = compInfo.SectionRight;

            if (compInfo.EntityLeft != null)
            {
                leftText = compInfo.EntityLeft.Text;

                foreach (string entityDetail in compInfo.EntityDetails)
                {
                    leftText += @" - " + entityDetail; // -123456.4 - 112345.6 - ALARP Crit             
                }

                if (compInfo.Modification != SoobMatrixComparer.CompareInfo.Modifications.None)
                {
                    // Modified entries are always prefixed with the modification text, even when
                    // the section description is empty.
                    leftText = SoobMatrixComparer.CompareInfo.ModificationToPrettyText(compInfo.Modification) + ": " + leftSectionDescription + getValueInParenIfRequired(leftSectionDescription, ": ") + leftText;
                }
                else
                {
                    // Unmodified entries with an empty description keep the bare entity text and
                    // details.
                    if (leftSectionDescription.Length > 0)
                    {
                        leftText = leftSectionDescription + getValueInParenIfRequired(leftSectionDescription, ": ") + leftText;
                    }
                }
                // The trailing space is removed by the Trim when the cell is filled, so it only
                // matters when property diffs follow.
                leftText += @" "; // Close out parenthetic expression
                foreach (string propDiffs in compInfo.PropertyDiffs)
                {
                    leftText = leftText + propDiffs + @" "; 
                }
            }

            // We are either showing both sides, or only the left side. We should never have an empty EntityLeft and a 
            // full EntityRight.
            
            if (compInfo.EntityRight != null)
            {
                //Right Side:
                rightText = compInfo.EntityRight.Text;
                foreach (string entityDetail in compInfo.EntityDetails)
                {
                    rightText = rightText + @" - " + entityDetail; // -123456.4 - 112345.6 - ALARP Crit             
                }

                if (compInfo.Modification != SoobMatrixComparer.CompareInfo.Modifications.None)
                {
                    rightText = SoobMatrixComparer.CompareInfo.ModificationToPrettyText(compInfo.Modification) + ": " + rightSectionDescription + getValueInParenIfRequired(rightSectionDescription, ": ") + rightText;
                }
                else
                {
                    if (rightSectionDescription.Length > 0)
                    {
                        rightText = rightSectionDescription + getValueInParenIfRequired(rightSectionDescription, ": ") + rightText;
                    }
                }
                rightText += @" "; // Close out parenthetic expression

                foreach (string propDiffs in compInfo.PropertyDiffs)
                {
                    // Only the right side labels each property diff as a prior value. The left
                    // side lists the same strings unlabelled.
                    rightText = rightText + @" Prior Value: " + propDiffs + @" ";
                }
            }

            // We left pad the text.. Two cells on "just" mix things up enough so that this stands out at a glance
            // and the reader doesn't need line after line of left padding which is very hard to read.
            string leftPad = ""; 
            // Only top-level rows get the extra leading space, which sets them apart from nested
            // rows.
            if (recursionLevel == 0)
            {
                leftPad = @" "; 
            }

            // Write the cells in the row
            cells[cellForLeftText].Value = leftPad + @" " + leftText.Trim();
            cells[cellForRightString].Value = leftPad + @" " + rightText.Trim();
            
            // The parent row is written before its children, so rows come out depth-first, each
            // under its parent. Recursion depth follows the CompareInfo tree with no limit.
            docx.WriteTableRow(cells);
            // Then write this child's children:
            int recurseLevelForChildren = recursionLevel + 1;
            foreach (SoobMatrixComparer.CompareInfo childComp in compInfo.ChildCompareInfos)
            {
                WriteCompareInfo(childComp, recurseLevelForChildren, docx);
            }
        }

        /// <summary>
        /// Returns the separator only when the description has non-whitespace text and the
        /// separator is not null. Otherwise it returns an empty string, so no dangling ": "
        /// appears.
        /// </summary>
        private string getValueInParenIfRequired(string str1, string str2)
        {
            if (str1 == null || str1.Trim().Length == 0
                || str2 == null)
            {
                return "";
            }

            return str2;
        }

        #endregion
    }
}
